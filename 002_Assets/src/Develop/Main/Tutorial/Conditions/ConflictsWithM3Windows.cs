/*
 * Window conflict condition given as EWindowType values, each cast to M3WindowType before it
 * reaches the base condition. AllWindowsExcept builds a condition that conflicts with every
 * EWindowType except those given.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using NorleTia.WinSystem;
using Tutorial.Base.Conditions;
using UI.Windows.Match3;

namespace Tutorial.Conditions
{
    public class ConflictsWithM3Windows : ConflictsWithWindows
    {
        public ConflictsWithM3Windows(params EWindowType[] windows)
            : base(windows.Convert<EWindowType, WindowType>(w => (M3WindowType) w).ToArray())
        {
        }

        public static ConflictsWithM3Windows AllWindowsExcept(params EWindowType[] windows)
        {
            // For example, excluding one value from an enum of five leaves four conflicting
            // windows.
            var types = ((EWindowType[])Enum.GetValues(typeof(EWindowType))).Where(w => !windows.Contains(w)).ToArray();
            return new ConflictsWithM3Windows(types);
        }
    }
}
