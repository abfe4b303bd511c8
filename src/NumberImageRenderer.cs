/*
 * Shows a number as digit images (Sprites/number0 to number9) on the stage number panel, to the
 * right of ImageTextStageNo. Each digit is 54 wide, and the row starts 27 further left for each
 * digit past the first, as GameSceneManager moves the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberImageRenderer : MonoBehaviour
{
	public void Render(int number)
	{
		GameObject panelStageNo = GameObject.Find("CanvasGame/PanelStageNo");
		Vector3 textPosition = GameObject.Find("CanvasGame/PanelStageNo/ImageTextStageNo").transform.localPosition;
		string digits = number.ToString();

		for(int i = 0; i < digits.Length; i++)
		{
			GameObject digit = new GameObject("Number" + (i + 1));
			RectTransform rectTransform = digit.AddComponent<RectTransform>();
			rectTransform.sizeDelta = new Vector2(54f, 80f);
			digit.transform.SetParent(panelStageNo.transform);
			digit.transform.localPosition = textPosition + new Vector3(150f - 27f * (digits.Length - 1) + 54f * i, 0f, 0f);
			Image image = digit.AddComponent<Image>();
			image.sprite = Resources.Load<Sprite>("Sprites/number" + digits[i]);
		}
	}
}
