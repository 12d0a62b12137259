/*
 * Has no members of its own and only adds a component type.
 */
using UnityEngine;

public class CorrectAngle : MonoBehaviour
{
}
