/*
 * Unity asset that stores a raw byte array in its data field.
 */
using UnityEngine;

namespace Assets.Scripts.M3.AI
{
    public class ByteArrayAsset : ScriptableObject
    {
        public byte[] data;
    }
}
