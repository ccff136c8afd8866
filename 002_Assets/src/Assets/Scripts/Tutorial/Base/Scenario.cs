/*
 * Tutorial scenario that is itself an animation: steps added with AddAnimation play one after
 * another when Play is called. The execution context supplies the view and looks up named tutorial
 * objects. Disposables registered for shutdown are disposed together with the scenario, so steps
 * can tie their cleanup to its lifetime. After Dispose, Play does nothing and inProgress reports
 * false.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using M3.Animations;
using UnityEngine;

namespace Tutorial.Base
{
    public sealed class Scenario : ICompositeOfAnimations, IAnimation, IDisposable
    {
        private readonly AnimationsPlayedOneByOne _animations = new AnimationsPlayedOneByOne();
        /// <summary>
        /// A set, so registering the same object twice still disposes it only once.
        /// </summary>
        private readonly HashSet<IDisposable> _registeredForShutdown = new HashSet<IDisposable>();

        private readonly ITutorialExecutionContext _context;
        private bool _disposeCalled;

        public Scenario([NotNull] ITutorialExecutionContext context)
        {
            if (context == null) throw new ArgumentNullException("context");
            _context = context;
        }

        public ITutorialExecutionContext context
        {
            get { return _context; }
        }

        public ITutorialView view
        {
            get { return _context.view; }
        }

        [NotNull]
        public TutorialObject GetTutorialObject([NotNull] string objectName)
        {
            if (string.IsNullOrEmpty(objectName)) throw new ArgumentException("Value cannot be null or empty.", "objectName");

            var tutorialObject = _context.GetTutorialObject(objectName);
            if (tutorialObject == null)
            {
                // Throws instead of returning null, so callers can use the result directly.
                throw new InvalidOperationException("Cant find TutorialObject: " + objectName);
            }
            return tutorialObject;
        }

        public T AddAnimation<T>(T animation) where T : class, IAnimation
        {
            return _animations.AddAnimation(animation);
        }

        public void Play()
        {
            if (_disposeCalled) return;
            _animations.Play();
        }

        public bool inProgress
        {
            get
            {
                if (_disposeCalled) return false;
                return _animations.inProgress;
            }
        }

        public void RegisterForShutdown([NotNull] IDisposable disposable)
        {
            if (disposable == null)  throw new ArgumentNullException("disposable");
            _registeredForShutdown.Add(disposable);
        }

        public void UnregisterForShutdown([NotNull] IDisposable disposable)
        {
            // Removing an object that was never registered has no effect.
            _registeredForShutdown.Remove(disposable);
        }

        public void Dispose()
        {
            // Set first, so Play and inProgress stop at once, even while the disposables are
            // running.
            _disposeCalled = true;
            _animations.Clear();
            _registeredForShutdown.ForEach(x => x.Dispose());
            // Emptied so a second Dispose does not dispose the same objects again.
            _registeredForShutdown.Clear();
        }
    }
}
