/*
 * Keeps a list of cameras with only one active at a time, reachable through a static instance.
 * Init resets to the first camera, points every follower under the second camera at the given
 * transform and puts the audio-listener follower on the active camera; NextCamera then cycles
 * through the list.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public static CameraController current;
    public Camera[] listCamera;
    private int indexNowCamera;
    public FollowTransformPositionScript AudioListiner;

    #region Properties

    public Camera main
    {
        get
        {
            return listCamera[indexNowCamera];
        }
    }

    #endregion



    public void Init(Transform WatchPointManikin)
    {
        current = this;

        DeactivateAllCameras();
        indexNowCamera = 0;

        // Needs at least two cameras. The true argument also finds inactive children, which
        // matters because every camera was just deactivated.
        var componentsWithInterface = listCamera[1].GetComponentsInChildren<IFollowTransform>(true);
        for (int i = 0; i < componentsWithInterface.Length; i++)
        {
            componentsWithInterface[i].SetTarget = WatchPointManikin;
        }

        AudioListiner.SetTarget = listCamera[indexNowCamera].transform;
        ActivateMainCamera();
    }

    public void DeactivateAllCameras()
    {
        for (int i = 0; i < listCamera.Length; i++)
        {
            listCamera[i].gameObject.SetActive(false);
        }
    }

    public void ActivateMainCamera()
    {
        listCamera[indexNowCamera].gameObject.SetActive(true);
    }

    public void NextCamera()
    {
        DeactivateAllCameras();
        // Wraps around, e.g. with two cameras index 1 becomes (1 + 1) % 2 = 0.
        indexNowCamera = (indexNowCamera + 1) % listCamera.Length;
        AudioListiner.TargetTransform = listCamera[indexNowCamera].transform;
        ActivateMainCamera();
    }

    public Camera GetCamera(int id)
    {
        return listCamera[id];
    }
}
