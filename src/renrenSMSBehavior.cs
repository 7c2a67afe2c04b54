/*
 * Empty MonoBehaviour with no members of its own.
 */
using UnityEngine;

using ValmeviaSDK.SMS;

public class renrenSMSBehavior : MonoBehaviour
{
}
