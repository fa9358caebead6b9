/*
 * Finds a game object among this object and its descendants by a slash-separated path, checking
 * the last segment against each transform's name and then walking up through parents to match the
 * earlier segments.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static GameObject FindDeep(this GameObject self, string name, bool includeInactive = true)
    {
        // includes self, so a one-segment path equal to this object's name returns this object.
        var transforms = self.GetComponentsInChildren<Transform>(includeInactive);
        var names = name.Split('/');
        foreach (var transform in transforms)
        {
            // name of the last game object matches
            if (transform.name == names[names.Length - 1])
            {
                var currentTransform = transform;
                var hasNameMatched = true;

                // check all parents match
                for (int i = 1, len = names.Length; i < len; i++)
                {
                    // no name match
                    if (currentTransform.parent == null || currentTransform.parent.name != names[names.Length - 1 - i])
                    {
                        // a missing parent or any differing name rejects this candidate, but the
                        // search goes on with later transforms that have the same name.
                        hasNameMatched = false;
                        break;
                    }

                    currentTransform = currentTransform.parent;
                }

                if (!hasNameMatched) continue;
                
                return transform.gameObject;
            }
        }
        // reached when no transform's parent chain ends with every segment of the path.
        return null;
    }
}
