/*
 * An empty subclass that gives the Logo UI set its own component type.
 */
using UnityEngine;

public class LogoUIHandlerScript : NUIObjectSetHandlerScript {}
