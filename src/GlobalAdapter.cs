/*
 * Holds a GlobalInfo reference so scene objects can reach that config.
 */
using UnityEngine;

public class GlobalAdapter : MonoBehaviour
{
    public GlobalInfo Global;
}
