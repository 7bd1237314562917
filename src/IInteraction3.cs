/// <summary>
/// Marks the interaction assets of Pelnovan.Behaviors.
/// </summary>
public interface IInteraction3
{
}
