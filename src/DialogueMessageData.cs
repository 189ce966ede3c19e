/*
 * Serializable subclass adding nothing to MessageData, giving it its own type.
 */
using System;

[Serializable]
public class DialogueMessageData : MessageData
{
}
