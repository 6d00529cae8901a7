/*
 * A script with no members: attached, it adds no behaviour.
 */
using UnityEngine;

public class TickAnim : MonoBehaviour
{
}
