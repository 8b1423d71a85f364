/*
 * A debug overlay listing the UI objects under the mouse. Each frame, while printLog is on, it
 * raycasts through the current EventSystem and writes each hit's hierarchy path, one per line,
 * into a Text, which stays hidden while printLog is off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using UnityEngine.EventSystems;

public class RaycastObjectList : UIBehaviour 
{
    [SerializeField]
    private Text text;

    [SerializeField]
    private bool printLog = false;

    private void Update()
    {
        this.text.enabled = printLog;

        if (!printLog || EventSystem.current == null)
        {
            return;
        }

        var pointerEventData = new PointerEventData(EventSystem.current);
        pointerEventData.position = Input.mousePosition;

        var raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerEventData, raycastResults);

        var sb = new StringBuilder();

        raycastResults.ForEach(result =>
        {
            var stack = new Stack<string>();

            var parent = result.gameObject.transform;

            // The loop stops at the root without pushing it, so for a hit Button under
            // Canvas/Panel the stack holds Panel over Button and the output is "Panel/Button".
            while (parent.parent != null)
            {
                stack.Push(parent.name);

                parent = parent.parent;
            }

            // The last name is left on the stack for AppendLine, so each path ends with a newline
            // instead of a slash.
            while (stack.Count > 1)
            {
                sb.AppendFormat("{0}/", stack.Pop());                
            }

            sb.AppendLine(stack.Pop());
        });

        this.text.text = sb.ToString();

    }
}
