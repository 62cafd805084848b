using UnityEngine;

// The social buttons: VK when ru, FB otherwise.
public class SocialButtons : MonoBehaviour {
    public bool ru;
}
