/*
 * Object pool whose AudioSources are all components on one host GameObject.
 */
using UnityEngine;

namespace NorleTia.Audio
{
    public class AudioSourcePool : ObjectsPool<AudioSource>
    {
        private readonly GameObject _parentGameObject;

        public AudioSourcePool(GameObject gameObject)
        {
            _parentGameObject = gameObject;
        }

        /// <summary>
        /// Each new pooled source is another AudioSource added to the same host object.
        /// </summary>
        protected override AudioSource createObject()
        {
            return _parentGameObject.AddComponent<AudioSource>();
        }

        /// <summary>
        /// Destroys only the component; the host GameObject stays.
        /// </summary>
        protected override void destroyObject(AudioSource aObj)
        {
            Object.Destroy(aObj);
        }
    }
}
