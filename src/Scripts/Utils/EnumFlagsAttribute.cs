/*
 * An empty Unity PropertyAttribute with no data, used to mark fields.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute
{
}
