/*
 * Declares an engine component type with no fields, methods or behaviour.
 */
using UnityEngine;

public class HR_ModApplier : MonoBehaviour { }
