/*
 * Holds composite format strings for conversion-failure messages, filled by three, four or five
 * arguments from {0} onward.
 */
using UnityEngine;

public static class ExtensionsConst {
    public const string kMsgWith3Args = "Fail to convert (key<{0}>>) to {1}. \nError: {2}";
    public const string kMsgWith4Args = "Fail to convert (key<{0}>, value<{1}>) to {2}. \nError: {3}";
    public const string kMsgWith5Args = "Fail to convert (key<{0}>, value<{1}>) to {2}<{3}>. \nError: {4}";
}
