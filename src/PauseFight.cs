/*
 * Empty component; its Start and Update do nothing.
 */
using UnityEngine;

public class PauseFight : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    }
}
