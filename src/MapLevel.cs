/*
 * Holds the weather enum that Level uses for multiplayer weather.
 */
using UnityEngine;

public class MapLevel : MonoBehaviour
{
	public enum WeatherType { Sunny, Foggy, Rainy, Snowy }
}
