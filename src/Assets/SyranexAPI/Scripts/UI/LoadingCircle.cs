/*
 * Spins the attached transform at 200 degrees per second around negative Z. Meanwhile it pulses
 * CircleImage's fill between 0 and 1 on a sine wave with a period of about 6.3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts.UI
{
    public class LoadingCircle : MonoBehaviour
    {
        public Image CircleImage;
        
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
            transform.Rotate(-Vector3.forward * Time.deltaTime * 200);
            CircleImage.fillAmount = Mathf.Sin(Time.time) / 2 + 0.5f;
        }
    }
}
