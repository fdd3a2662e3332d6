/*
 * Empty marker whose presence in a scene switches PairConnectorScript to visibility-checked
 * linking.
 */
using UnityEngine;

public class PairConnectorsSwitchBehaviour : MonoBehaviour
{
    private void Start()
    {

    }
}
