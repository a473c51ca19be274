/*
 * Pairs an image string with a local position as a Vector3.
 */
using UnityEngine;

public class MappingInfo
{
    public string image;
    public Vector3 localPos;
}
