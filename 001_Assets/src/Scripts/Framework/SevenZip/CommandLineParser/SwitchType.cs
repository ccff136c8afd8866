using SevenZip.CommandLineParser;

namespace SevenZip.CommandLineParser
{
    /// <summary>
    /// The different types of possible command switches.
    /// </summary>
    public enum SwitchType
    {
        /// <summary>
        /// A simple switch which takes no parameters.
        /// Like -s or /enable
        /// </summary>
        Simple,
        /// <summary>
        /// A special switch that takes no parameters and can be inversed by adding
        /// a postminus.
        /// Like: -s-
        /// </summary>
        PostMinus,
        /// <summary>
        /// A switch that requires a parameter, it may not exist directly after the
        /// switch but it can be proceeded by a postfix.
        /// Like: -r=dir, -r-=dir, -r:dir
        /// </summary>
        LimitedPostString,
        /// <summary>
        /// A switch that requires a parameter, it may exist directly after the
        /// switch and can be preceeded and proceeded by a postfix.
        /// Like -r*-dir
        /// </summary>
        UnLimitedPostString,
        /// <summary>
        /// A switch that may or may not take a parameter
        /// and doesnt need a prefix to be recognised.
        /// </summary>
        PostChar
    }
}
