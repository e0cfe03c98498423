using UnityEngine;

/// <summary>
/// The camera points of a car: 0 behind it, 1 the driver's seat, then the others.
/// </summary>
public class VehicleCameras : MonoBehaviour
{
	public Transform[] cameras;
}
