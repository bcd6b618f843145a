/*
 * Declares an RTBase subclass with no members of its own.
 */
using UnityEngine;

public class WaterHeightUtil : RTBase
{

}
