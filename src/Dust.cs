/*
 * Spawns a dust effect at this transform's position and rotation every timeInstantiate seconds.
 * Instances come from a pool that grows whenever none of its instances is inactive.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dust : MonoBehaviour
{

    public GameObject goDust;
    private float lastTime;
    private List<GameObject> listDust = new List<GameObject>();

    public float timeInstantiate = 5;

    void Update()
    {
        lastTime += Time.deltaTime;
        if (lastTime >= timeInstantiate)
        {
            lastTime = 0;
            GameObject goGust = GetDust();

            goGust.transform.position = transform.position;
            goGust.transform.eulerAngles = transform.eulerAngles;
            goGust.SetActive(true);
        }
    }



    GameObject GetDust()
    {
        if (listDust.Count == 0)
        {
            GameObject goGust = Instantiate(goDust);
            listDust.Add(goGust);
            
            return goGust;
        }
        else
        {
            // Returns the first inactive instance. Active ones are still in use, so a new copy is
            // made and pooled when every instance is active.
            foreach (var item in listDust)
            {
                if (!item.activeSelf)
                    return item;
            }

            GameObject goGust = Instantiate(goDust);
            listDust.Add(goGust);
            return goGust;
        }
    }


}
