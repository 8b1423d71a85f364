/*
 * Makes sure an object named Execution exists when this component wakes; if the scene has none, it
 * creates one with an InitialExecution set to the MVEditorBootstrap name.
 */
using Melvezo;
using UnityEngine;

public class FirstAwake : MonoBehaviour
{
    void Awake()
    {
        // Create the initialization machine. 
        var execution = GameObject.Find( "Execution" );
        if ( execution == null )
        {
            execution = new GameObject( "Execution" );
            // The object stays inactive while the component is added, so InitialExecution's Awake
            // runs on activation, after BootstrapName is set.
            execution.SetActive( false );          
            var initExec = execution.AddComponent<InitialExecution>();
            initExec.BootstrapName = "MVEditorBootstrap";
            execution.SetActive( true );
        }
    }
}
