/*
 * Component whose Awake is empty; it performs no work.
 */
using I2.Loc;
using UnityEngine;
public class Loader : MonoBehaviour 
{
	void Awake()
	{
	}
}
