/*
 * Drifts a UI text away from a world anchor while fading it out. Awake picks a random offset
 * direction. Each physics step then lerps the alpha toward 0 and the offset toward its target. The
 * text is destroyed once the alpha drops below 0.1, or when the anchor or main camera is missing.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingText : MonoBehaviour
{
	[HideInInspector]
	public GameObject anchorGo;
	public float speed = 1;
	public float fadeSpeed = 1;
	public float offsetDistance = 0;

	Vector3 curOffset = Vector3.zero;
	Vector3 finalOffset;

	Text text;
	Color textColor;

	void Awake()
	{
		// The integer Range excludes its maximum, so y is from 0 to 358 and the drift never points
		// downward.
		finalOffset = new Vector2(Random.Range(-359, 359), Random.Range(0, 359)).normalized;

		finalOffset *= offsetDistance;

		text = GetComponent<Text>();
		textColor = GetComponent<Text>().color;
	}

	void FixedUpdate()
	{
		if (!anchorGo)
		{
			Destroy(gameObject);
			return;
		}

		// Lerping toward 0 gives exponential decay. With fadeSpeed 1 and a 0.02 step, alpha falls
		// by 2% each step, reaching 0.1 after about 114 steps.
		textColor.a = Mathf.Lerp(textColor.a, 0, Time.fixedDeltaTime * fadeSpeed);
		text.color = textColor;


		if (Camera.main == null)
		{
			Destroy(gameObject);
			return;
		}

		transform.position = Camera.main.WorldToScreenPoint(anchorGo.transform.position + curOffset);

		curOffset = Vector3.Lerp(curOffset, finalOffset, Time.fixedDeltaTime * speed);

		if (textColor.a < 0.1)
			Destroy(gameObject);
	}
}
