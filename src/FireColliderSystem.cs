/*
 * Casts a ray along this object's forward axis every frame and reacts to the nearest hit that
 * matters. Sight-trigger buttons get focus, objects with a fire tag make the player fire, and
 * objects with a view tag get an OnView message. A laser line and a gizmo are recoloured to show
 * which case won. lastActivatedObject remembers the focused button, so focus can be taken away
 * when the ray leaves it or moves to another object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FireColliderSystem : MonoBehaviour {
    public Ray CurrentRaycast { get; private set; }
    public LayerMask RaycastLayermask;
    public LayerMask ShootingLayerMask;
    public LayerMask UILayerMask;
    public List<string> interestedFireTags = new List<string>();
    public List<string> interestedViewTags = new List<string>();
    private float raycastLength = 30f;

    private GameObject lastActivatedObject;

    public GameObject crosshairGo;
    public LineRenderer laserRender;

    public bool test;

    Color gizmoColor = Color.green;
	void OnDrawGizmos () {
        if (freshRaycast)
        {
            Gizmos.color = gizmoColor;
            Gizmos.DrawLine(CurrentRaycast.origin, CurrentRaycast.origin + CurrentRaycast.direction * raycastLength);
            // Cleared after drawing, so the line only shows when CheckRaycast has run since the
            // last gizmo pass.
            freshRaycast = false;
        }
	}

    bool freshRaycast;

    private void sendFocusToAllTriggers(BaseSightTrigger[] triggers, bool value)
    {
        if (triggers != null)
        {
            foreach (BaseSightTrigger bst in triggers)
                bst.Focus = value;
        }
    }

    /// <summary>
    /// Removes focus from the children's triggers as well, while CheckRaycast gives focus only to
    /// the components on the hit object itself.
    /// </summary>
    private void sendFocusToAllTriggers(GameObject go, bool value)
    {
        if (go != null)
            this.sendFocusToAllTriggers(go.GetComponentsInChildren<BaseSightTrigger>(), value);
    }

    private void CheckRaycast()
    {
        var pos = transform.position;
        CurrentRaycast = new Ray(pos, transform.forward);
        gizmoColor = Color.green;

        if (laserRender != null)
        {
            // The laser starts at the first psList entry of the player's current weapon and by
            // default ends 4 units along the ray.
            laserRender.SetPosition(0, PlayerHero.instance.currentWeapon.View.psList[0].transform.position);
            laserRender.SetPosition(1, CurrentRaycast.GetPoint(4f));
            laserRender.sharedMaterial.SetColor("_EmisColor", Color.green);
        }
        var hits = new List<RaycastHit>(Physics.RaycastAll(CurrentRaycast, raycastLength, RaycastLayermask));
        freshRaycast = true;
        // RaycastAll returns hits in no set order, so they are sorted by distance from the origin
        // and the loop handles the nearest first.
        hits.Sort(
            delegate(RaycastHit x, RaycastHit y)
            {
                var xDist = Vector3.Distance(pos, x.point);
                var yDist = Vector3.Distance(pos, y.point);

                if (xDist > yDist) return 1;
                else if (yDist > xDist) return -1;

                return 0;
            }
        );

        if (hits.Count < 1)
        {
            this.sendFocusToAllTriggers(lastActivatedObject, false);
            lastActivatedObject = null;
        }
        if (crosshairGo != null)
        {
            if (hits.Count < 1)
                SetCrossHair(raycastLength);
            else
                SetCrossHair(hits[0].distance);
        }
        else
        {
            Debug.LogWarning("don't set crosshairGo in FireCollSystem");
        }
        foreach (var hit in hits)
        {
            var go = hit.collider.gameObject;
            var breakOut = false;

            // Hits on layers in UILayerMask skip the button check; the mask is inverted, so a
            // layer-5 object passes only if bit 5 is clear in UILayerMask.
            if (((1 << go.layer) & ~UILayerMask.value) != 0)
            {
                // first check if we're looking at buttons
                var triggers = go.GetComponents<BaseSightTrigger>();
                if (triggers != null && triggers.Length > 0)
                {
                    breakOut = true;
                    gizmoColor = Color.magenta;
                    if (laserRender != null)
                    {
                        laserRender.SetPosition(1, hit.point);
                        laserRender.sharedMaterial.SetColor("_EmisColor", Color.magenta);
                    }

                    if (go != lastActivatedObject)
                    {
                        this.sendFocusToAllTriggers(lastActivatedObject, false);
                        this.sendFocusToAllTriggers(triggers, true);

                        lastActivatedObject = go;
                    }
                }
            }

            // A button stops the loop at once and leaves focus on it.
            if (breakOut)
                break;

            // removing focus from previous objects if it's not a button:
            this.sendFocusToAllTriggers(lastActivatedObject, false);

            // Any non-button hit clears the focused button, even if this hit is neither a fire nor
            // a view target and the loop goes on to a farther hit.
            lastActivatedObject = null;

            if (interestedFireTags.Contains(go.tag))
            {
                gizmoColor = Color.red;
                if (laserRender != null)
                {
                    laserRender.SetPosition(1, hit.point);
                    laserRender.sharedMaterial.SetColor("_EmisColor", Color.red);
                }
                if (PlayerHero.instance != null)
                    PlayerHero.instance.Fire();

                breakOut = true;
            }
            // Not an else: a tag in both lists fires and also sends OnView, and the view colour is
            // the one shown.
            if (interestedViewTags.Contains(go.tag))
            {
                gizmoColor = Color.blue;
                if (laserRender != null)
                {
                    laserRender.SetPosition(1, hit.point);
                    laserRender.sharedMaterial.SetColor("_EmisColor", Color.blue);
                }
                go.SendMessage("OnView", gameObject, SendMessageOptions.DontRequireReceiver);
                breakOut = true;
            }

            if (breakOut)
                break;
                
        }
    }

    // Update is called once per frame
    void Update()
    {
        CheckRaycast();
    }
    void SetCrossHair(float dist)
    {
    }
}
