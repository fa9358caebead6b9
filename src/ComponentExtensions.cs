/*
 * Searches the component's object and all its descendants for one reached by a slash-separated
 * path, whose last segment is the object's own name and whose earlier segments must name its
 * parents, going upward.
 */
using UnityEngine;

public static class ComponentExtensions
{
    public static GameObject FindDeep(this Component self, string name, bool includeInactive = true)
    {
        var transforms = self.GetComponentsInChildren<Transform>(includeInactive);
        // for "Body/Arm/Hand", a transform named Hand matches only if its parent is Arm and that
        // parent's own parent is Body.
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
                        hasNameMatched = false;
                        break;
                    }

                    currentTransform = currentTransform.parent;
                }

                if (!hasNameMatched) continue;
                
                // the first match in array order wins, and since the parent walk can go past self,
                // leading segments may name self or its ancestors.
                return transform.gameObject;
            }
        }
        return null;
    }
}
