/*
 * Holds a single event ID, hashed from the string OnClickGoToOtherMap.
 */
using AlkaidEngine;

public static class ViewEvent
{
    public static readonly int OnRequestToOtherMap = StringId.StringToHash("OnClickGoToOtherMap");
}
