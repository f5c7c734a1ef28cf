/*
 * Pins a UI image over a world object each frame by projecting anchorGo plus offset into screen
 * space. It is shown only while the anchor's collider bounds touch the main camera's view frustum.
 * When DontShowWhenBlocked is set, it also requires a raycast toward the player's head to hit an
 * object whose root is tagged Player. Hiding sets the CanvasRenderer alpha to 0 and deactivates
 * every child. The image is destroyed once the anchor is gone.
 */
using UnityEngine;

public class FloatingImage : MonoBehaviour
{
	public GameObject anchorGo;
    public Vector3 offset;
    public bool DontShowWhenBlocked;

	void Start()
	{
        // Moves the image under the first Canvas that FindObjectOfType returns, so its screen
        // position is read in that canvas's space.
        transform.parent = FindObjectOfType<Canvas>().transform;
    }

	void Update()
	{
        if (DontShowWhenBlocked)
        {
            if (!anchorGo)
            {
                Destroy(gameObject);
                return;
            }

            if (CanBeSeenByCamera(anchorGo))
            {
                // Aims at a point 0.2 below the top of the player's CharacterController, measured
                // from the player's transform position.
                Vector3 playerPos = RoomMultiplayerMenu.instance.Player.transform.position + new Vector3(0, RoomMultiplayerMenu.instance.Player.GetComponent<CharacterController>().height - 0.2f, 0);

                RaycastHit hit;
                Physics.Raycast(anchorGo.transform.position + offset, playerPos - (anchorGo.transform.position + offset), out hit, Mathf.Infinity);

                // If the ray hits nothing, hit.collider is null and the image is hidden, the same
                // as when something blocks the view.
                if (hit.collider && hit.collider.transform.root.CompareTag("Player"))
                {
                    gameObject.GetComponent<CanvasRenderer>().SetAlpha(255);
                    transform.position = Camera.main.WorldToScreenPoint(anchorGo.transform.position + offset);

                    for (int i = 0; i < transform.GetChildCount(); i++)
                    {
                        transform.GetChild(i).gameObject.SetActive(true);
                    }
                }
                else
                {
                    gameObject.GetComponent<CanvasRenderer>().SetAlpha(0);
                    for (int i = 0; i < transform.GetChildCount(); i++)
                    {
                        transform.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                gameObject.GetComponent<CanvasRenderer>().SetAlpha(0);
                for (int i = 0; i < transform.GetChildCount(); i++)
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (!anchorGo)
            {
                Destroy(gameObject);
                return;
            }

            if (CanBeSeenByCamera(anchorGo))
            {
                gameObject.GetComponent<CanvasRenderer>().SetAlpha(255);
                transform.position = Camera.main.WorldToScreenPoint(anchorGo.transform.position + offset);

                for (int i = 0; i < transform.GetChildCount(); i++)
                {
                    transform.GetChild(i).gameObject.SetActive(true);
                }
            }
            else
            {
                gameObject.GetComponent<CanvasRenderer>().SetAlpha(0);
                for (int i = 0; i < transform.GetChildCount(); i++)
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

   /// <summary>
   /// Returns false when there is no main camera. The object needs a Collider, whose world bounds
   /// are tested against the six frustum planes.
   /// </summary>
   public bool CanBeSeenByCamera(GameObject obj)
    {
        if (Camera.main == null)
            return false;

        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);

        if (GeometryUtility.TestPlanesAABB(planes, obj.GetComponent<Collider>().bounds))
        {
            return true;
        }

        return false;
    }
}
