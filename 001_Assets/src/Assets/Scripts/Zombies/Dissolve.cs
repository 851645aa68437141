using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 죽은 몬스터를 디졸브 셰이더로 녹여 없앤다.
public class Dissolve : MonoBehaviour
{
    public float delayTime = 1.5f;
    public float dissolveTime = 2.0f;

    public void TriggerDissolve()
    {
        StartCoroutine(CoDissolve());
    }

    IEnumerator CoDissolve()
    {
        yield return new WaitForSeconds(delayTime);

        List<Material> listMaterial = new List<Material>();
        if (AMoviePlayer.R() != null && AMoviePlayer.R().DissolveShader != null)
        {
            foreach (Renderer kRenderer in GetComponentsInChildren<Renderer>())
            {
                Material kMaterial = AMoviePlayer.R().GetDissolveMateral();
                kMaterial.mainTexture = kRenderer.material.mainTexture;
                kRenderer.material = kMaterial;
                listMaterial.Add(kMaterial);
            }
        }

        float startTime = Time.time;
        while (Time.time - startTime < dissolveTime)
        {
            float ratio = (Time.time - startTime) / dissolveTime;
            foreach (Material kMaterial in listMaterial)
            {
                kMaterial.SetFloat("_SliceAmount", ratio);
            }
            yield return new WaitForSeconds(0.02f);
        }

        Destroy(gameObject);
    }
}
