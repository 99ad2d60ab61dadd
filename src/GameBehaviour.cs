using System.Collections;
using UnityEngine;
namespace Planetbase
{
	// Game controller.
	public class GameBehaviour : MonoBehaviour
	{
		private void OnGUI()
		{
			// check whether an error message should be displayed, in which case nothing else should be rendered
			if (ErrorManager.hasErrorOcurred())
			{
				ErrorManager.render();
			}
			else
			{
				GameManager.getInstance().onGui();
			}
		}
		private void FixedUpdate()
		{
			// check whether an error message is being displayed, in which case game updates should be stopped, effectively 'pausing' the game
			if (!ErrorManager.hasErrorOcurred())
			{
				GameManager.getInstance().fixedUpdate(Time.deltaTime);
				if (GameManager.getInstance().isEndOfFramePending())
				{
					StartCoroutine(onEndOfFrame());
				}
			}
		}
		private void Update()
		{
			// check whether an error message is being displayed, in which case updates should be stopped
			if (!ErrorManager.hasErrorOcurred())
			{
				GameManager.getInstance().update(Time.unscaledDeltaTime);
			}
		}
		private IEnumerator onEndOfFrame()
		{
			yield return new WaitForEndOfFrame();
			GameManager.getInstance().onEndOfFrame();
		}
		private void OnApplicationQuit()
		{
			GameManager.getInstance().onQuit();
		}
	}
}
