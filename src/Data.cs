/*
 * Keeps a single registry of the hero NPC and the containers that survives scene loads and is
 * reachable through the static it. Awake keeps the first instance and destroys later copies.
 * SaveIt and LoadIt pass a base key on to every container and to the hero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Data : MonoBehaviour
{
    public NPC hero;
    public NPC[] team;
    public Container[] container;
    public Pet[] pet;
    public House[] house;
    public static Data it;
    void Awake()
    {
        if(it)
        {
            Destroy(gameObject);
            return;
        }
        it = this;
        gameObject.name = "[Data]";
        DontDestroyOnLoad(gameObject);
        print("&&&&&&&&&&&& NEW DATA!");
      
    }
	// Update is called once per frame
	void Update()
    {
       
    }
    public NPC GetNPCData(string mode,string name = "")
    {
        if(mode == "hero")
        {
            return hero;
        }
        return null;
    }
    /// <summary>
    /// Matches the Unity object name, not the container's SaveName field.
    /// </summary>
    public Container GetContainerData(string name)
    {
        for(int i = 0;i < container.Length;i++)
        {
            if(name == container[i].name)
            {
                return container[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Returns 0 both when no container matches and when the matching one is empty.
    /// </summary>
    public int GetContainerCount(string name)
    {
        for(int i = 0;i < container.Length;i++)
        {
            if(name == container[i].name)
            {
                return container[i].items.Length;
            }
        }
        return 0;
    }
    public bool SaveIt(string name)
    {
        // Keys depend on array position. Base "s1" gives "s1DC0", "s1DC1" and so on, so reordering
        // container changes which saved data each entry loads.
        for(int i = 0;i < container.Length;i++)
        {
            container[i].SaveIt(name+"DC"+i);
        }
        hero.SaveIt(name+"HNPC");
        return true;
    }
    public bool LoadIt(string name)
    {
        for(int i = 0;i < container.Length;i++)
        {
            container[i].LoadIt(name+"DC"+i);
        }
        hero.LoadIt(name+"HNPC");
        return true;
    }
}
