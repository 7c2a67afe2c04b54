/*
 * Declares a void delegate type that takes one General argument.
 */
using UnityEngine;

public delegate void MessageLevelUp(General general);
