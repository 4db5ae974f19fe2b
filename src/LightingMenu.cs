using UnityEngine;

[RequireComponent(typeof(LightingManager))]
public class LightingMenu : MonoBehaviour
{
    private LightingManager manager;

    [SerializeField]
    private float Force = 1;

    void Awake()
    {
        manager = GetComponent<LightingManager>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Set in Start so LightingManager.Awake has already pruned nulls and sized its arrays.
        manager.Force = Force;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
