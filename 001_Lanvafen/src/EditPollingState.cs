using UnityEngine;

public class EditPollingState : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PollingState(string guid)
    {

    }

    void GetPersonalGoodsItem(string id)
    {
       

    }

    /// <summary>
    /// Both answers remove this component, so polling stops after either choice.
    /// </summary>
    void NoAction()
    {
        // Removes only this component; the GameObject stays.
        Destroy(transform.GetComponent<EditPollingState>());
    }

    void YesAction()
    {
        Destroy(transform.GetComponent<EditPollingState>());
    }
}
