/*
 * Cycles through a set of background renderers and keeps only the current one shown, with its
 * texture loaded from Resources. The count of objectives since the last switch and the current
 * index persist in PlayerPrefs. Reaching _NumObjectiveToSwitch objectives advances the index with
 * wrap-around and sets a pending "BgrndUpdate" flag. Pressing play consumes the flag and swaps the
 * displayed background; exiting an objective while the flag is pending triggers TheGame's last
 * arrow and the thunder animation.
 */
using System;
using System.Collections;
using UnityEngine;

public class BackgroundLoader : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {

        // Clearing the flag is safe here because UpdateBgrnd applies the saved index directly.
        m_nNumCompletedObj = PlayerPrefs.GetInt("BgrndNum", 0);
        m_nCurrentBgrIndex = PlayerPrefs.GetInt("BgrndIndex", 0);

        PlayerPrefs.SetInt("BgrndUpdate", 0);
        UpdateBgrnd(m_nCurrentBgrIndex);

        TheGame.EventObjectiveAchieved += EvObjectiveAchieved;
        GameMenu.EventBtnExitObjectivePressed += EvBtnExitObjectivePressed;
        GameMenu.EventBtnPlayPressed += EvUpdateBackground;
    }

    void OnDestroy()
    {
        TheGame.EventObjectiveAchieved -= EvObjectiveAchieved;
        GameMenu.EventBtnExitObjectivePressed -= EvBtnExitObjectivePressed;
        GameMenu.EventBtnPlayPressed -= EvUpdateBackground;
    }

    void OnApplicationPause(bool bPause)
    {
        // Once ObjectiveCurrIndex reaches 49, pausing counts as an achieved objective and resuming
        // applies any pending switch.
        if (SaveGame.ObjectiveCurrIndex >= 49)
        {
            if (bPause)
            {
                EvObjectiveAchieved(string.Empty);
            }
            else
            {
                EvUpdateBackground();
            }
        }
    }

    void EvBtnExitObjectivePressed()
    {
        if (PlayerPrefs.GetInt("BgrndUpdate", 0) == 1)
        {
            TheGame.singleton.EvLastArrow();
            _WhiteThunder.Play();
        }
    }


    IEnumerator DelayUpdateBgrnd()
    {
        yield return new WaitForSeconds(0.3f);
        EvUpdateBackground();
    }

    void EvObjectiveAchieved(string strName)
    {
        {
            m_nNumCompletedObj += 1;

            // With the default 5, the fifth objective resets the count to 0 and advances the
            // index; with three entries, index 2 wraps to 0.
            if (m_nNumCompletedObj >= _NumObjectiveToSwitch)
            {
                m_nNumCompletedObj = 0;
                m_nCurrentBgrIndex += 1;

                if (m_nCurrentBgrIndex >= _ResourceData.Length)
                {
                    m_nCurrentBgrIndex = 0;
                }

                PlayerPrefs.SetInt("BgrndUpdate", 1);
            }

            // Both values are saved on every call, so progress survives a restart.
            PlayerPrefs.SetInt("BgrndNum", m_nNumCompletedObj);
            PlayerPrefs.SetInt("BgrndIndex", m_nCurrentBgrIndex);
        }
    }

    void EvUpdateBackground()
    {
        // The flag is consumed once, so repeated play presses do not reload.
        if (PlayerPrefs.GetInt("BgrndUpdate", 0) == 1)
        {
            UpdateBgrnd(m_nCurrentBgrIndex);
            PlayerPrefs.SetInt("BgrndUpdate", 0);
        }
    }

    /// <summary>
    /// Every entry except nIndex has its texture unloaded and is hidden; the selected one is loaded
    /// and shown.
    /// </summary>
    void UpdateBgrnd(int nIndex)
    {
        for (int i = 0; i < _ResourceData.Length; ++i)
        {
            if (i != nIndex)
            {
                UnloadTexture(i);
                _ResourceData[i]._Renderer.gameObject.SetActive(false);
            }
            else
            {
                LoadBackground(i);
                _ResourceData[i]._Renderer.gameObject.SetActive(true);
            }
        }
    }

    void LoadBackground(int nIndex)
    {
        Material coMaterial = _ResourceData[nIndex]._Renderer.material; // returns new cloned instance of materia, so textures COULD have been unloaded
        Texture coTexture = coMaterial.mainTexture;

        if (coTexture)
        {
            // A texture whose name differs from the stored path is unloaded and replaced. Both
            // material slots 0 and 1 receive it, so each renderer needs at least two materials.
            if (coTexture.name != _ResourceData[nIndex]._TexturePath)
            {
                _ResourceData[nIndex]._Renderer.materials[0].mainTexture = null;
                _ResourceData[nIndex]._Renderer.materials[1].mainTexture = null;
                Resources.UnloadAsset(coTexture);// unloadas asset if asset exist
                coTexture = Resources.Load(_ResourceData[nIndex]._TexturePath) as Texture;
                _ResourceData[nIndex]._Renderer.materials[0].mainTexture = coTexture;
                _ResourceData[nIndex]._Renderer.materials[1].mainTexture = coTexture;
            }
        }
        else
        {
            coTexture = Resources.Load(_ResourceData[nIndex]._TexturePath) as Texture;
            _ResourceData[nIndex]._Renderer.materials[0].mainTexture = coTexture;
            _ResourceData[nIndex]._Renderer.materials[1].mainTexture = coTexture;
        }
    }

    void UnloadTexture(int nIndex)
    {
        Texture coTexture = _ResourceData[nIndex]._Renderer.material.mainTexture;

        if (coTexture)
        {
            // Both slots are cleared before UnloadAsset so no material still references the
            // texture.
            _ResourceData[nIndex]._Renderer.materials[0].mainTexture = null;
            _ResourceData[nIndex]._Renderer.materials[1].mainTexture = null;
            Resources.UnloadAsset(coTexture);// unloadas asset if asset exist
        }
    }

    /// <summary>
    /// Editor menu action on shared materials; only entries with no texture are filled.
    /// </summary>
    [ContextMenu("Load All")]
    public void LoadAll()
    {
        for (int i = 0; i < _ResourceData.Length; ++i)
        {
            Material coShardMaterial = _ResourceData[i]._Renderer.sharedMaterial;
            Texture coTexture = coShardMaterial.mainTexture;

            if (coTexture == null)
            {
                coTexture = Resources.Load(_ResourceData[i]._TexturePath) as Texture;
                _ResourceData[i]._Renderer.sharedMaterials[0].mainTexture = coTexture;
                _ResourceData[i]._Renderer.sharedMaterials[1].mainTexture = coTexture;
            }
        }
    }

    /// <summary>
    /// Clears shared-material textures without calling UnloadAsset.
    /// </summary>
    [ContextMenu("Unload All")]
    public void UnloadAll()
    {
        for (int i = 0; i < _ResourceData.Length; ++i)
        {
            Texture coTexture = _ResourceData[i]._Renderer.sharedMaterial.mainTexture;

            if (coTexture)
            {
                _ResourceData[i]._Renderer.sharedMaterials[0].mainTexture = null;
                _ResourceData[i]._Renderer.sharedMaterials[1].mainTexture = null;
            }
        }
    }

    /// <summary>
    /// Pairs a renderer with the Resources path of its texture.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        public Renderer _Renderer;
        public string _TexturePath;
    }

    public Animation _WhiteThunder;
    public int _NumObjectiveToSwitch = 5;
    public Data[] _ResourceData;
    private int m_nCurrentBgrIndex;
    private int m_nNumCompletedObj;


}
