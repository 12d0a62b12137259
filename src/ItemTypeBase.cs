/*
 * A serializable class with no members, usable only as a type or a base class.
 */
using System;

[Serializable]
public class ItemTypeBase
{
}
