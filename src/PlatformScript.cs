using UnityEngine;

public class PlatformScript : MonoBehaviour {

    [SerializeField]
    Transform parentForCars;

    GameObject activeCar;

    /// <summary>
    /// Shows one car at a time by destroying the previous one.
    /// </summary>
    public void ShowNewCar(int idCar)
    {
        if (activeCar != null)
            Destroy(activeCar);

        Transform g = (activeCar = Instantiate(CarsList.GetCarInfo(idCar).PrefabPlatformCar, parentForCars)).transform;

        // Resets the local transform so the prefab sits at the mount point whatever its saved
        // pose.
        g.localPosition = g.localEulerAngles = Vector3.zero;
        g.localScale = Vector3.one;
    }
}
