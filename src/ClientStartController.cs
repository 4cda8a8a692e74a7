using UnityEngine;
using UnityEngine.UI;

public class ClientStartController : MonoBehaviour
{

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame

    private void Update()
    {

    }

    /// <summary>
    /// The button must sit beside a sibling named "Country" holding a Dropdown, under a ServerInfo
    /// parent.
    /// </summary>
    public void buttonConnectToServer(Button button)
    {
        Immortal.setCountry(button.transform.parent.FindChild("Country").GetComponent<Dropdown>().value);
        NetworkManager.connectToServer(button.GetComponentInParent<ServerInfo>().info);
    }
}
