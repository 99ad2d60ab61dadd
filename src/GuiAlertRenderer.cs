/*
 * Draws a pulsing full-screen yellow or red overlay while an alert is active. update advances a
 * phase timer that render turns into the overlay's alpha, and going back to no alert resets the
 * phase so the next alert fades in from transparent.
 */
using UnityEngine;

namespace Planetbase
{
	public class GuiAlertRenderer
	{
		public GuiAlertRenderer()
		{}

		public void render( AlertState alertState )
		{
			if(alertState!=AlertState.NoAlert)
			{
				// Maps the phase to an alpha between 0 and 1. At mTime 0, sin(-π/2) is -1, giving
				// alpha 0; at mTime π it reaches 1.
				float alpha = (Mathf.Sin(mTime-Mathf.PI*0.5f)+1f)*0.5f;
				Texture2D overlay = alertState==AlertState.YellowAlert ? ResourceList.getInstance().OverlayYellowAlert :
																			ResourceList.getInstance().OverlayRedAlert;
				GUI.color = new Color(1f,1f,1f,alpha);
				GUI.DrawTexture( new Rect(0f,0f,Screen.width,Screen.height), overlay );
				// Restores the default tint so later GUI drawing is not drawn translucent.
				GUI.color = Color.white;
			}
		}

		public void update( AlertState alertState, float timeStep )
		{
			// Update animation time.
			if(alertState==AlertState.NoAlert)
			{
				mTime = 0f;
			}
			else
			{
				const float speed = 3f;
				// At speed 3 one full pulse takes 2π/3, about 2.1 time units. The modulo keeps
				// mTime within [0, 2π).
				mTime = (mTime + timeStep*speed) % (2f*Mathf.PI);
			}
		}

		float mTime = 0;
	}
}
