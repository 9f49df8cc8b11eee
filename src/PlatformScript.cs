/*
 * Shows the selected car on the garage platform. It replaces the previous model with that car's
 * platform prefab, reset under parentForCars.
 */
using UnityEngine;

public class PlatformScript : MonoBehaviour {

    [SerializeField]
    Transform parentForCars;

    GameObject activeCar;

    public void ShowNewCar(int idCar)
    {
        if (activeCar != null)
            Destroy(activeCar);

        Transform carTransform = (activeCar = Instantiate(CarsList.GetCarInfo(idCar).PrefabPlatformCar, parentForCars)).transform;

        // The chained assignment zeroes both local position and rotation.
        carTransform.localPosition = carTransform.localEulerAngles = Vector3.zero;
        carTransform.localScale = Vector3.one;
    }
}
