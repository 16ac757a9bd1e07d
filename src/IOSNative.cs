/*
 * Shared delimiter and end marker for parsing native reply strings.
 */
using UnityEngine;

public class IOSNative {

	public const string DATA_SEPARATOR = "|";
	public const string END_OF_LINE = "endofline";

}
