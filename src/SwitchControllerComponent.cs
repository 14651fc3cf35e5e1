/*
 * Swaps the third-person object between its HeadPointToMove and BatmanThirdPersonMovement
 * components, which Awake fetches. The enable and disable hooks call RegisterEvents, whose body is
 * empty.
 */
using UnityEngine;

public class SwitchControllerComponent : MonoBehaviour
{
    bool bUsingDPadControlScheme;
    public GameObject ThirdPersonObject;
    private HeadPointToMove HTMComp;
    private BatmanThirdPersonMovement BTPMComp;
    
    void Start ()
    {
	}
	// Update is called once per frame
	void Update ()
    {
	}
    public void OnEnable()
    {
        RegisterEvents(true);
    }
    public void OnDisable()
    {
        RegisterEvents(false);
    }
    void RegisterEvents(bool InRegister)
    {
    }
    void Awake()
    {
        bUsingDPadControlScheme = true;
        HTMComp = ThirdPersonObject.GetComponent<HeadPointToMove>();
        BTPMComp = ThirdPersonObject.GetComponent<BatmanThirdPersonMovement>();
    }
    void SwitchControllerTypes()
    {
        // The flag starts true, so the first switch enables HeadPointToMove and disables the
        // other; each call then flips it.
        if(bUsingDPadControlScheme)
        {
            BTPMComp.enabled = false;
            HTMComp.enabled = true;
        }
        else
        {
            HTMComp.enabled = false;
            BTPMComp.enabled = true;
        }
        bUsingDPadControlScheme = !bUsingDPadControlScheme;
    }
}
