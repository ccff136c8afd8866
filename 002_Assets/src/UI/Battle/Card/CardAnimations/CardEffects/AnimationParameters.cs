/*
 * A string-keyed bag of animation parameters tied to the owner object given at construction.
 */
using System.Collections.Generic;

namespace AnimationSystem
{
    public class AnimationParameters : IAnimationParameters
    {
        public enum ParamsKeys
        {
            playWitoutDelay
        }

        private readonly object _owner;
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public AnimationParameters(object owner)
        {
            _owner = owner;
        }

        public void AddParameter(string key, object value)
        {
            // The indexer, unlike Dictionary.Add, replaces the value of a duplicate key instead of
            // throwing.
            _parameters[key] = value;
        }
    }
}
