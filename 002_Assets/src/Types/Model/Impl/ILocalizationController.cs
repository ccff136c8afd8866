/*
 * Current locale id, an IEnumerator-based Init, a locale change by language string, and a change
 * event.
 */
using System;
using System.Collections;

namespace Model
{
    public interface ILocalizationController
    {
        string currentLocaleId { get; }

        event Action OnLocaleChanged;

        IEnumerator Init();

        void ChangeLocale(string lang);
    }
}
