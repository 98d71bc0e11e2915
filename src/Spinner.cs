/*
 * Serializable set of int choices for three spinner parts and their colours, plus an epic flag.
 */
using System;

[Serializable]
public class Spinner
{
    public int mainRotatingPart;

    public int secondaryRotatingPart;

    public int staticPart;

    public int mainPartColor;

    public int secondaryPartColor;

    public int staticPartColor;

    public bool isEpic;
}
