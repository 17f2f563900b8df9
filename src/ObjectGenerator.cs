/*
 * Holds one public count, roadsPassed, which the run tests read from the newest road's spawner.
 */
using UnityEngine;

public class ObjectGenerator : MonoBehaviour
{
	public int roadsPassed;
}
