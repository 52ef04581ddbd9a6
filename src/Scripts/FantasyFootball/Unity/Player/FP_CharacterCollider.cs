/*
 * Prints a console message whenever a collider enters this trigger.
 */
using UnityEngine;

public class FP_CharacterCollider : MonoBehaviour
{
    void Start()
    {

    }

    void OnTriggerEnter(Collider collider)
    {
        print("CharacterBump");
    }

}
