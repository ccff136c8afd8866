/*
 * Base for dialogue views. Subclasses display a speaker and a line in ShowDialogue, and Tap raises
 * OnTap so that code waiting on the dialogue can continue.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.Journey
{
    public abstract class BasicJourneyDialogue : MonoBehaviour
    {
        public event Action OnTap;

        public abstract void ShowDialogue(string charName, string text);
        
        [UsedImplicitly]
        public void Tap()
        {
            OnTap.Fire();
        }
    }
}
