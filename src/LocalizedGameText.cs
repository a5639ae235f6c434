using UnityEngine;

/// <summary>
/// A concrete LocalizableText with no changes, so the base behavior can be added as a component.
/// </summary>
public class LocalizedGameText : LocalizableText
{
}
