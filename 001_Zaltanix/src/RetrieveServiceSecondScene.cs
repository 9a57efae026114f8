/*
 * Logs whether Zenject filled the SceneService field, writing both the missing and the found case
 * at error level.
 */
using Zenject;
using UnityEngine;

public class RetrieveServiceSecondScene : MonoBehaviour
{
    [Inject]
    SceneService service;

    [Inject]
    void OnInject()
    {
        if(service == null)
        {
            Debug.LogError("No está el servicio");
        }
        else
        {
            Debug.LogError("Servicio encontrado");
        }
    }
}
