/*
 * Every frame, in the editor too, copies each group's gradient onto the color over lifetime of
 * every particle system in that group.
 */
using UnityEngine;
[ExecuteInEditMode]
public class particleColorChanger : MonoBehaviour
{
    [System.Serializable]
    public class colorChange
    {
        public string Name;
        public ParticleSystem[] colored_ParticleSystem;
        public Gradient customer_Gradient;
    }
    public colorChange[] colorChangeList;

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < colorChangeList.Length; i++) {
            for (int j = 0; j < colorChangeList[i].colored_ParticleSystem.Length; j++) {
                // colorOverLifetime is a module struct bound to its system, so setting color on
                // this copy still updates the particle system.
                var col = colorChangeList[i].colored_ParticleSystem[j].colorOverLifetime;
                col.color = colorChangeList[i].customer_Gradient;
            }
        }
    }
}
