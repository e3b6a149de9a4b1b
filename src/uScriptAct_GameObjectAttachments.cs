using UnityEngine;

//uScript Generated Code - Build 1.0.3001
#pragma warning disable 1591

/// <summary>
/// Adds game object to attachments only for parent. If there is no attachements object it will create new one.
/// </summary>
[NodePath("Actions/Attachements")]

[FriendlyNameAttribute("Add Attachment", "")]
public class uScriptAct_AddAttachmentToGameObject : uScriptLogic
{

  public bool Out { get { return true; } }

    public void AddGameObject(
            GameObject target,
            string name,
            GameObject go)
    {
        // GetComponent returns the existing component when there is one, so a target never gains a
        // second GameObjectsAttachements; AddComponent runs only when none is present. Unity's ==
        // is used, since a missing component can come back as a placeholder that only equals null.
        var c = target.GetComponent<GameObjectsAttachements>();
        if (c == null)
            c = target.AddComponent<GameObjectsAttachements>();

        // AddComponent can return null when the component cannot be added, so the node logs and
        // skips rather than throwing.
        if (c == null)
        {
            Debug.LogError(string.Format("GameObjectsAttachements not present in {0}", target.name));
            return;
        }

        c.AddAttachement(name, go);
    }
}

[NodePath("Actions/Attachements")]

[FriendlyNameAttribute("Get Attachment", "")]
public class uScriptAct_GetAttachmentFromGameObject : uScriptLogic
{

  public bool Out { get { return true; } }



    /// <summary>
    /// Gets game object from attachment from parent object. target - parent where to get , name - name of attachment, go -  result gameobject
    /// </summary>
    public void GetGameObject(
            GameObject target,
            string name,
            out GameObject go)
    {
        // A null target takes the same logged path as a missing component, and go is set to null
        // on that path.
        var c = target != null ? target.GetComponent<GameObjectsAttachements>() : null;

        if (c == null)
        {
            Debug.LogError(string.Format("GameObjectsAttachements not present in {0}", target != null ? target.name : "null"));
            go = null;
            return;
        }

        // The attachment is fetched by name as a GameObject; what comes back for an unknown name
        // is up to GetAttachement.
        go = c.GetAttachement<GameObject>(name);
    }
}

#pragma warning restore 1591
