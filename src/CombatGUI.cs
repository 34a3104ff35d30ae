/*
 * Attaching this MonoBehaviour has no effect, as all its methods are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class CombatGUI : MonoBehaviour
{
    public CombatGUI()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
