/// <summary>
/// Holds the SE and BGM volume levels saved as the game setting.
/// </summary>
public class GameSetting {

	public float SE;
	public float BGM;

	public GameSetting() {
	}

}
