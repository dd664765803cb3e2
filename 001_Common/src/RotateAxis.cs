/*
 * Spins the object continuously by adding _axis degrees per second to its local Euler angles. For
 * example, (0, 0, 90) turns a quarter circle per second around z.
 */
using UnityEngine;

public class RotateAxis : MonoBehaviour
{
    #region Unity Properties
    [SerializeField]
    private Vector3 _axis;
    #endregion

    private Transform _myTransform;

    private void Awake()
    {
        _myTransform = transform;
    }

    private void Update()
    {
        _myTransform.localEulerAngles += _axis * Time.deltaTime;
    }
}
