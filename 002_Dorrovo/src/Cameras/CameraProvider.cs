/*
 * Looks up the main camera and its follow component when Initialize runs; Follow stays null
 * without a camera or component, and SetActive does nothing without a camera.
 */
using Dorrovo.LoggerModule;
using UnityEngine;

namespace Dorrovo.Cameras
{
    public sealed class CameraProvider
    {
        public Camera Camera { get; private set; }
        public CameraFollow Follow { get; private set; }

        public void Initialize()
        {
            Camera = Camera.main;

            if (Camera)
            {
                Follow = Camera.GetComponent<CameraFollow>();
            }
            else
            {
                LogProvider.LogError($"Can't find main camera");
            }
        }

        public void SetActive(bool isActive)
        {
            if (Camera)
            {
                Camera.gameObject.SetActive(isActive);
            }
        }
    }
}
