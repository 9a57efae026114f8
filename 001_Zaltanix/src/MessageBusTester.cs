/*
 * Scene component whose Start and Update hooks run no code.
 */
using UnityEngine;
using Zaltanix.Kernel;
using Zaltanix.Messaging;


public class MessageBusTester : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
