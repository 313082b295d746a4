/// <summary>
/// The state loading hands over to; the main game it would load lies outside this program.
/// </summary>
public class StateMainLoading : ScreenView
{
}
