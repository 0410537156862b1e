/*
 * A MonoBehaviour whose Update does nothing each frame.
 */
using UnityEngine;

public class ScreenshotTaker : MonoBehaviour
{
	private void Update()
	{
	}
}
