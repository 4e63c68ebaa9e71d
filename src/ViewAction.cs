/*
 * Every checkTime seconds, finds colliders on viewMask within fieldOfViewRadius that lie within
 * fieldOfViewRange degrees of forward. It keeps those a ray reaches with no other collider in
 * front and sends each of them OnView. It then sends the list of seen colliders to target and to
 * every object in targetList through methodName.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ViewAction:MonoBehaviour {

    public GameObject target;

    public LayerMask viewMask;

    public float fieldOfViewRange = 10;
    public float fieldOfViewRadius = 2f;

    public float checkTime = 1;
    private float _checkTimer;

    public List<GameObject> targetList=new List<GameObject>();
    public List<string> interestedTags=new List<string>();

    public string methodName="ViewAct";

	// Use this for initialization
	void Awake ()
	{
	    _checkTimer = checkTime;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    _checkTimer -= Time.deltaTime;
        if (_checkTimer <= 0)
        {
            _checkTimer = checkTime;

            List<Collider> checkedList=new List<Collider>();
            List<Collider> potentialList=new List<Collider>();
            var coll = Physics.OverlapSphere(transform.position, fieldOfViewRadius, viewMask);
            // An empty interestedTags list means no tag filter is applied.
            bool doCheck = interestedTags.Count != 0;
            foreach (var c in coll)
            {
                if (doCheck)
                {
                    if(!interestedTags.Contains(c.tag))
                        continue;
                }

                Vector3 temp=c.transform.position-transform.position;
                var angle = Vector3.Angle(temp, transform.forward);

                 // fieldOfViewRange is a half-angle: with 10, the cone is 20° across.
                 if (angle < fieldOfViewRange)
                    potentialList.Add(c);
            }

            foreach (var p in potentialList)
            {
                RaycastHit hit;
                var dir = (p.transform.position - transform.position).normalized;
                var ray = new Ray(transform.position,dir);
                var hits = Physics.Raycast(ray, out hit, fieldOfViewRadius, viewMask);
                // The first collider along the ray must be the candidate itself, so anything on
                // viewMask that is nearer blocks it.
                if (hits && hit.collider==p)
                {
                    Debug.DrawLine(transform.position,p.transform.position);
                    checkedList.Add(p);
                    p.SendMessage("OnView", gameObject, SendMessageOptions.DontRequireReceiver);
                }
            }


            // Sent on every check, with an empty list when nothing is seen.
            if (target != null)
                target.SendMessage(methodName, checkedList, SendMessageOptions.DontRequireReceiver);
            foreach (var go in targetList)
            {
                go.SendMessage(methodName,checkedList,SendMessageOptions.DontRequireReceiver);
            }
        }
	}

}
