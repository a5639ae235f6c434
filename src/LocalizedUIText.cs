/// <summary>
/// A LocalizableText type that adds no members of its own.
/// </summary>
public class LocalizedUIText : LocalizableText {
}
