/// <summary>
/// Button subclass that adds nothing to AbstractButton's behavior.
/// </summary>
public class GameSettings : AbstractButton {

}
