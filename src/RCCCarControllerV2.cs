/*
 * Declares an engine component type with no fields, methods or behaviour.
 */
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour { }
