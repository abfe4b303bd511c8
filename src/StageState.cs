/// <summary>
/// ステージ状態を保持しておくクラス
/// </summary>
public class StageState {

	public int[] StageStateList;

	public StageState() {
	}

}
