using Pelnovan;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityStandardAssets.SceneUtils
{
    public class PlaceTargetWithMouse : MonoBehaviour
    {
        public float surfaceOffset = 1.5f;
        public GameObject setTargetOn;

        // Update is called once per frame
        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                RaycastHit hitInfo;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitInfo))
                {
                    // Lifts the target off the hit surface along its normal by surfaceOffset
                    // units.
                    transform.position = hitInfo.point + hitInfo.normal*surfaceOffset;
                    if (setTargetOn != null)
                    {
                        // SendMessage logs an error if nothing on setTargetOn has a SetTarget
                        // method.
                        setTargetOn.SendMessage("SetTarget", transform);
                    }
                }
            }
        }
    }
}
