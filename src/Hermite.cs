/*
 * Drives a closed chain of link objects along six cubic Hermite segments. Their end points follow
 * four wheel contact points and two other transforms. Each Update places t1 to t4 and the wheel
 * meshes from rays under the wheel colliders, then measures each segment with GetSplineLenght,
 * which also stores ten per-section lengths. A shared offset, advanced by VSensor2's speed, slides
 * all links around the loop at even spacing. Each link's distance is mapped to a segment and then,
 * section by section, to a curve parameter before the link is positioned and turned toward its
 * neighbours. Start must run first to build the splines and links.
 */
using System;
using UnityEngine;

[Serializable]
public class Hermite : MonoBehaviour
{
    public Hermite()
    {
        // Nine interior sample parameters plus both ends give eleven points and ten chords per
        // segment, which matches Spline.sectionLength.
        section = new float[9];
        sectionPoints = new Vector3[11];
        splines = new Spline[6];
        numberOfLinks = 30;
    }

    public virtual void Start()
    {
        section[0] = 0.1F;
        section[1] = 0.2F;
        section[2] = 0.3F;
        section[3] = 0.4F;
        section[4] = 0.5F;
        section[5] = 0.6F;
        section[6] = 0.7F;
        section[7] = 0.8F;
        section[8] = 0.9F;
        // Segments chain t5, t4, t3, t2, t1, t6 and back to t5, so the last ends where the first
        // begins and the path is closed. Splines hold the transforms themselves, so the curves
        // follow them as they move.
        splines[0] = new Spline(t5, t4, sWeight[0], tWeight[0]);
        splines[1] = new Spline(t4, t3, sWeight[1], tWeight[1]);
        splines[2] = new Spline(t3, t2, sWeight[2], tWeight[2]);
        splines[3] = new Spline(t2, t1, sWeight[3], tWeight[3]);
        splines[4] = new Spline(t1, t6, sWeight[4], tWeight[4]);
        splines[5] = new Spline(t6, t5, sWeight[5], tWeight[5]);
        // Links are spawned once at linkHolder and parented to it. The per-link arrays below are
        // sized from links so their indices line up.
        links = new Transform[numberOfLinks];
        for (int i = 0; i < numberOfLinks; ++i)
        {
            GameObject newLink = (GameObject) Instantiate(link, linkHolder.position, Quaternion.identity);
            newLink.transform.parent = linkHolder;
            links[i] = newLink.transform;
        }
        sector = new int[links.Length];
        startOffset = new float[links.Length];
        currOffset = new float[links.Length];
    }

    public virtual void Update()
    {
        // A grounded wheel whose ray hits within radius plus suspension distance gets its contact
        // point at the hit and its mesh one radius above it. Otherwise both hang at full
        // suspension travel below the collider.
        if (wCollider1.isGrounded && Physics.Raycast(wCollider1.transform.position, - wCollider1.transform.up, out hit1,  wCollider1.radius + wCollider1.suspensionDistance)) {
                t1.position = hit1.point;
                wheel1.position = hit1.point + wCollider1.radius * wCollider1.transform.up;
            }
        else {
                t1.position = wCollider1.transform.position - (wCollider1.transform.up * (wCollider1.suspensionDistance + wCollider1.radius));
                wheel1.position = wCollider1.transform.position - (wCollider1.suspensionDistance * wCollider1.transform.up);
            }
        if (wCollider2.isGrounded && Physics.Raycast(wCollider2.transform.position, - wCollider2.transform.up, out hit2,  wCollider2.radius + wCollider2.suspensionDistance)) {
                t2.position = hit2.point;
                wheel2.position = hit2.point + wCollider2.radius * wCollider2.transform.up;
            }
        else {
                t2.position = wCollider2.transform.position - (wCollider2.transform.up * (wCollider2.suspensionDistance + wCollider2.radius));
                wheel2.position = wCollider2.transform.position - (wCollider2.suspensionDistance * wCollider2.transform.up);
            }
        if (wCollider3.isGrounded && Physics.Raycast(wCollider3.transform.position, - wCollider3.transform.up, out hit3,  wCollider3.radius + wCollider3.suspensionDistance)) {
                t3.position = hit3.point;
                wheel3.position = hit3.point + (wCollider3.radius * wCollider3.transform.up);
            }
        else {
                t3.position = wCollider3.transform.position - (wCollider3.transform.up * (wCollider3.suspensionDistance + wCollider3.radius));
                wheel3.position = wCollider3.transform.position - (wCollider3.suspensionDistance * wCollider3.transform.up);
            }
        if (wCollider4.isGrounded && Physics.Raycast(wCollider4.transform.position, - wCollider4.transform.up, out hit4,  wCollider4.radius + wCollider4.suspensionDistance)) {
                t4.position = hit4.point;
                wheel4.position = hit4.point + wCollider4.radius * wCollider4.transform.up;
            }
        else {
                t4.position = wCollider4.transform.position - (wCollider4.transform.up * (wCollider4.suspensionDistance + wCollider4.radius));
                wheel4.position = wCollider4.transform.position - (wCollider4.suspensionDistance * wCollider4.transform.up);
            }
        // Weights are re-read every frame, so editing sWeight or tWeight reshapes the loop live.
        // Both arrays need six entries.
        splines[0].s = sWeight[0];
        splines[0].t = tWeight[0];
        splines[1].s = sWeight[1];
        splines[1].t = tWeight[1];
        splines[2].s = sWeight[2];
        splines[2].t = tWeight[2];
        splines[3].s = sWeight[3];
        splines[3].t = tWeight[3];
        splines[4].s = sWeight[4];
        splines[4].t = tWeight[4];
        splines[5].s = sWeight[5];
        splines[5].t = tWeight[5];
        // Lengths are recomputed every frame because the wheel end points moved. Placing links
        // with last frame's lengths would space them wrongly.
        totalLength = 0;
        for (int pI = 0; pI < splines.Length; pI++) {
            totalLength += GetSplineLenght(splines[pI]);
        }
        for (int pI = 0; pI < splines.Length; pI++) {
            splines[pI].scale = 1/splines[pI].length;
        }
        // Links are spaced evenly by measured length, e.g. a 15 m loop with 30 links puts one
        // every 0.5 m.
        dist = totalLength/links.Length;
        // Travel is speed times frame time, applied with a negated sign. C# % keeps the dividend's
        // sign, so vOffset stays within one loop length either side of zero.
        vOffset += (-theVSensorScript.currentSpeed)*Time.deltaTime;
        vOffset %= totalLength;
        for (int pI = 0; pI < links.Length; pI++) {
            startOffset[pI] = pI*dist;
            currOffset[pI] = startOffset[pI] + vOffset;
            currOffset[pI] = currOffset[pI]%totalLength;
            // A negative remainder is wrapped into range, e.g. -1.2 on a 15 m loop becomes 13.8.
            if (currOffset[pI] < 0) {
                currOffset[pI] = currOffset[pI] + totalLength;
            }
            // Finds the segment whose cumulative range holds the offset and makes the offset local
            // to it. With lengths 3 and 2, an offset of 4 lands in segment 1 at 1. Anything past
            // segment 4 falls to segment 5.
            if (currOffset[pI] < splines[0].length) {
                sector[pI] = 0;
            }
            else {
                if (currOffset[pI] < (splines[0].length + splines[1].length)) {
                    sector[pI] = 1;
                    currOffset[pI] = currOffset[pI] - splines[0].length;
                }
                else {
                    if (currOffset[pI] < (splines[0].length + splines[1].length + splines[2].length)) {
                        sector[pI] = 2;
                        currOffset[pI] = currOffset[pI] - (splines[0].length + splines[1].length);
                    }
                    else {
                        if (currOffset[pI] < (splines[0].length + splines[1].length + splines[2].length + splines[3].length)) {
                            sector[pI] = 3;
                            currOffset[pI] = currOffset[pI] - (splines[0].length + splines[1].length + splines[2].length);
                        }
                        else {
                            if (currOffset[pI] < (splines[0].length + splines[1].length + splines[2].length + splines[3].length + splines[4].length)) {
                                sector[pI] = 4;
                                currOffset[pI] = currOffset[pI] - (splines[0].length + splines[1].length + splines[2].length + splines[3].length);
                            }
                            else {
                                sector[pI] = 5;
                                currOffset[pI] = currOffset[pI] - (splines[0].length + splines[1].length + splines[2].length + splines[3].length + splines[4].length);
                            }
                        }
                    }
                }
            }
            // Walks the ten sections, each spanning 0.1 of the parameter, and interpolates t
            // linearly inside the one holding the offset. With sections of 0.3 and an offset of
            // 0.45, t is 0.1 + (0.1 / 0.3) × 0.15 = 0.15.
            float l = 0;
            float oldl = 0;
            float sLength = 1f/(section.Length + 1);
            float tOld = 0;
            for (int i = 0; i < splines[sector[pI]].sectionLength.Length; i++) {
                l = l + splines[sector[pI]].sectionLength[i];
                if (currOffset[pI] < l) {
                    t = tOld + ((sLength/(l - oldl))*(currOffset[pI] - oldl));
                    break;
                }
                else {
                    tOld = tOld + sLength;
                    oldl = l;
                }
            }
            // These are the Hermite basis terms. h1 and h2 weight the end positions; h3 and h4
            // weight the start and target forward vectors scaled by s and t. At t 0 the point is
            // the start, and at t 1 it is the target.
            h1 = 2*Mathf.Pow(t, 3) - 3*Mathf.Pow(t, 2) + 1;
            h2 = -2*Mathf.Pow(t, 3) + 3*Mathf.Pow(t, 2);
            h3 = Mathf.Pow(t, 3) - 2*Mathf.Pow(t, 2) + t;
            h4 = Mathf.Pow(t, 3) - Mathf.Pow(t, 2);
            links[pI].position = (h1*splines[sector[pI]].start.position) + (h2*splines[sector[pI]].target.position) + (h3*splines[sector[pI]].start.forward*splines[sector[pI]].s) + (h4*splines[sector[pI]].target.forward*splines[sector[pI]].t);
        }
        // Each link faces from its previous to its next neighbour, wrapping at both ends to close
        // the loop. Its up vector points toward vectorUp.
        for (int pI = 0; pI < links.Length; pI++) {
            if (pI > 0 && pI < (links.Length - 1)) {
                links[pI].rotation = Quaternion.LookRotation(links[pI + 1].position - links[pI - 1].position,  vectorUp.position - links[pI].position);
            }
            else {
                if (pI == 0) {
                    links[pI].rotation = Quaternion.LookRotation(links[pI + 1].position - links[links.Length - 1].position,  vectorUp.position - links[pI].position);
                }
                else {
                    if (pI == (links.Length - 1)) {
                        links[pI].rotation = Quaternion.LookRotation(links[0].position - links[pI - 1].position,  vectorUp.position - links[pI].position);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Samples the curve at 0, the nine section parameters and 1, then sums the ten chord lengths.
    /// The total is stored in length and each chord in sectionLength before the total is returned.
    /// Spline is a class, so these writes land in the stored object that Update reads next.
    /// </summary>
    public virtual float GetSplineLenght(Spline spline)
    {
        float totalLength = 0;
        float pieceLength = 0;
        // Indices 0 and 10 are the end points; the loop fills 1 to 9.
        sectionPoints[0] = spline.start.position;
        sectionPoints[10] = spline.target.position;
        for (int i = 0; i < section.Length; i++) {
            h1 = (2 * Mathf.Pow(section[i], 3)) - (3 * Mathf.Pow(section[i], 2)) + 1;
            h2 = (-2 * Mathf.Pow(section[i], 3)) + (3 * Mathf.Pow(section[i], 2));
            h3 = Mathf.Pow(section[i], 3) - (2 * Mathf.Pow(section[i], 2)) + section[i];
            h4 = Mathf.Pow(section[i], 3) - Mathf.Pow(section[i], 2);
            sectionPoints[i + 1] = (h1 * spline.start.position) + (h2 * spline.target.position) + (h3 * spline.start.forward * spline.s) + (h4 * spline.target.forward * spline.t);
        }
        for (int i = 0; i < sectionPoints.Length - 1; i++) {
            pieceLength = Vector3.Distance(sectionPoints[i], sectionPoints[i + 1]);
            totalLength = totalLength + pieceLength;
            spline.sectionLength[i] = pieceLength;
        }
        spline.length = totalLength;
        return totalLength;
    }

    public Transform wheel1;

    public Transform wheel2;

    public Transform wheel3;

    public Transform wheel4;

    public WheelCollider wCollider1;

    public WheelCollider wCollider2;

    public WheelCollider wCollider3;

    public WheelCollider wCollider4;

    private RaycastHit hit1;

    private RaycastHit hit2;

    private RaycastHit hit3;

    private RaycastHit hit4;

    /// <summary>
    /// Tangent scales for each segment's start end, indexed like splines. tWeight does the same for
    /// target ends.
    /// </summary>
    public float[] sWeight;

    public float[] tWeight;

    private float[] section;

    private Vector3[] sectionPoints;

    private float totalLength;

    private float h1;

    private float h2;

    private float h3;

    private float h4;

    public Transform t1;

    public Transform t2;

    public Transform t3;

    public Transform t4;

    public Transform t5;

    public Transform t6;

    public Spline[] splines;

    public GameObject link;

    public Transform linkHolder;

    public int numberOfLinks;

    public VSensor2 theVSensorScript;

    public Transform[] links;

    public Transform tankObj;

    public Transform vectorUp;

    /// <summary>
    /// The segment index each link fell into this frame.
    /// </summary>
    private int[] sector;

    private float t;

    private float[] startOffset;

    /// <summary>
    /// Accumulated travel around the loop, shared by all links.
    /// </summary>
    private float vOffset;

    private float[] currOffset;

    private float dist;

    /// <summary>
    /// Holds one segment's end transforms, tangent weights and measured lengths. GetSplineLenght
    /// refreshes the lengths every frame.
    /// </summary>
    [Serializable]
    public class Spline
    {
        public Spline(Transform startTangent, Transform targetTangent, float sWeight, float tWeight)
        {
            start = startTangent;
            target = targetTangent;
            s = sWeight;
            t = tWeight;
            sectionLength = new float[10];
        }

        public float[] sectionLength;

        public float length;

        public float scale;

        public Transform start;

        public Transform target;

        public float s;

        public float t;
    }
}
