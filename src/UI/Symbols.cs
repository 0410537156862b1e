/*
 * Small UI components. ButtonSymbol writes a translated text into its first child Text.
 * ResourceSymbol shows the profile's amount of one resource, with commas, every frame once a
 * profile exists. TutorialObject only carries an id.
 */
using com.torvinex.pangolin.config;
using UnityEngine;
using UnityEngine.UI;

public class ButtonSymbol : MonoBehaviour
{
    public string TextId
    {
        set { GetComponentInChildren<Text>().text = Lang.Tran(value); }
    }
}

public class ResourceSymbol : MonoBehaviour
{
    public ResourceType Resource;

    public void SetTrackResource(ResourceType type)
    {
        Resource = type;
    }

    void Update()
    {
        if (App.HasProfile)
        {
            GetComponentInChildren<Text>().text = StringUtils.AddCommasToInt(App.Instance.Profile.Resources.Get(Resource));
        }
    }
}

public class TutorialObject : MonoBehaviour
{
    public string TutorialObjectID;
}
