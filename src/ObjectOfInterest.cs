/*
 * Marks something enemies may notice. Every interestTime seconds it sends AlertFrom to each
 * collider within alertRadius. IsInterestingFor tells whether an EnemyAI cares about its type and
 * has not yet visited it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ObjectOfInterest:MonoBehaviour
{
    public Type type;

    public bool isStatic = true;

    public float interestCoef = 1;
    public float interestTime = 1;
    public float alertRadius = 3;
    float interestingTimer;

    public List<EnemyAI> visitedList=new List<EnemyAI>();

    public bool IsInterestingFor(EnemyAI en)
    {
        // Enemies listed in visitedList are turned down even when the type matches.
        if (!en.interestList.Contains(this.type))
            return false;
        if(visitedList.Contains(en))
            return false;
        return true;
    }

    void Start()
    {
        interestingTimer = interestTime;
    }

    void Update()
    {
        interestingTimer-=Time.deltaTime;
        if (interestingTimer < 0)
        {
            Alert();
            // The timer is reset rather than reduced by interestTime, so any overshoot is dropped.
            interestingTimer = interestTime;
        }
    }


    public void Alert()
    {
        Collider[] collsInRadius = Physics.OverlapSphere(transform.position, alertRadius);
        foreach (var item in collsInRadius)
        {
            item.SendMessage("AlertFrom",this,SendMessageOptions.DontRequireReceiver);
        }
    }


    public enum Type
    {
        Visuial,Sound,Player
    }
}
