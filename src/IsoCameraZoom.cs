/*
 * An empty Unity component: it declares no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;

public class IsoCameraZoom : MonoBehaviour
{
}
