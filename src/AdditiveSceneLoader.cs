/*
 * As soon as the component wakes, adds the scene named in msz_SceneToLoad to the scenes already
 * loaded. The other Unity callbacks do nothing beyond a pause check and exist for subclasses to
 * override.
 */
using GameFramework;
using UnityEngine;

public class AdditiveSceneLoader : MonoBehaviour
{
    public string msz_SceneToLoad;
    
    protected virtual void Awake()
    {
        Application.LoadLevelAdditive(msz_SceneToLoad);
    }
    protected virtual void Start()
    {
        return;
    }
    protected virtual void OnDestroy()
    {
        return;
    }
    protected virtual void Update()
    {
		if(GameFlowManager.IsPaused() == true)
		{
			return;
		}
        return;
    }
    protected virtual void FixedUpdate()
    {
		if(GameFlowManager.IsPaused() == true)
		{
			return;
		}
        return;
    }
}
