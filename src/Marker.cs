/// <summary>
/// An empty internal class with no members, fields or behaviour.
/// </summary>
internal class Marker {
}
