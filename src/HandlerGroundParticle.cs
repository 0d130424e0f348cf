/*
 * On start, tints this ground particle system's start color to the current map's road type, either
 * asphalt or sand.
 */
using UnityEngine;

public class HandlerGroundParticle : MonoBehaviour {


    void Start()
    {
        ParticleSystem ptcl = this.transform.GetComponent<ParticleSystem>();
        switch (Map.Instance.RoadType)
        {
            case Map.roadType.Asphalt:
                ptcl.startColor = Map.Instance.Asphalt;
                break;
            case Map.roadType.Sand:
                ptcl.startColor = Map.Instance.Sand;
                break;
        }
    }

}
