/*
 * Callback receiving the Texture2D created to hold video frames.
 */
using UnityEngine;

namespace UMP.Interfaces
{
    public interface IPlayerTextureCreatedListener
    {
        void OnPlayerTextureCreated(Texture2D videoTexture);
    }
}
