/*
 * Applies a phase's two Pumpkinboy textures to every listed renderer and saves the phase so Start
 * can restore it.
 */
using UnityEngine;

public class PumpkinTextrures : MonoBehaviour {

	public Renderer[] Elementy;

	int m_nPhaseSet;

	public int PhaseSet {
		get { return m_nPhaseSet; }
	}

	// Use this for initialization
	void Start () {
	
		ChangeTexture(SecurePrefs.GetInt("PumpkinTexturePhase", 0));

	}

	public void ChangeTexture ( int phase )
	{
		phase = Mathf.Clamp(phase, 0, 8);
		// m_nPhaseSet starts at 0, so phase 0 on a fresh instance changes nothing.
		if ( phase != m_nPhaseSet )
		{
			Resources.UnloadAsset(Elementy[0].materials[0].GetTexture("_MainTex"));
			Resources.UnloadAsset(Elementy[0].materials[1].GetTexture("_MainTex"));

			// Phase 3 loads pumpkinboy_03_parts and pumpkinboy_03_light; material 0 takes the
			// parts texture, material 1 the light texture.
			Texture2D tx1 = Resources.Load("Pumpkinboy/pumpkinboy_" + phase.ToString("D2") + "_parts") as Texture2D;
			Texture2D tx2 = Resources.Load("Pumpkinboy/pumpkinboy_" + phase.ToString("D2") + "_light") as Texture2D;

			m_nPhaseSet = phase;

			for ( int m=0 ; m!=Elementy.Length ; m++ )
			{
				Elementy[m].materials[0].SetTexture("_MainTex", tx1);
				Elementy[m].materials[1].SetTexture("_MainTex", tx2);
			}

			SecurePrefs.SetInt("PumpkinTexturePhase", m_nPhaseSet);
		}
	}
}
