using UnityEngine;
namespace BriveVia
{
    /// <summary>
    /// Inside BriveVia.AI.Pathfinding, [Tooltip] binds to this class rather than to
    /// UnityEngine.TooltipAttribute.
    /// </summary>
    public class Tooltip : PropertyAttribute
    { public string EditorTooltip;
        public Tooltip(string EditorTooltip)
        {
            this.EditorTooltip = EditorTooltip;
        }
    }
}
