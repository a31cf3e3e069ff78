using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class Core : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
     
    }

    // Update is called once per frame
    void Update()
    {
       
    }
}
