/// <summary>
///   A layer of the board, the element type of NodeSystem.Layers. Nothing reads one yet, so it
///   holds nothing.
/// </summary>
public class NodeLayer
{
}
