/*
 * Plays one of an inspector-assigned set of audio sources by index. It stops this object's
 * animation while the renderer is off-screen and plays it again when the renderer becomes visible.
 */
using UnityEngine;

public class AudioSamplePlayer : MonoBehaviour 
{
    #region Public methods

    public void Play(int index)
    {
        // Indexes at or past the array length are ignored.
        if (index < _Samples.Length)
        {
            _Samples[index].Play();
        }
    }
    #endregion
	
    #region Private methods
	void OnBecameInvisible() 
    {		
        animation.Stop();
		
	}
	
	void OnBecameVisible() 
    {
        animation.Play();
	}
    
    void EvBtnPlayPressed()
    {
    }

    void EvBtnMainMenuPressed()
    {   
    }
    #endregion

    #region Variables
    public AudioSource[] _Samples;
    #endregion
}
