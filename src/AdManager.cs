/*
 * Component whose Start and Update callbacks are empty, so it does nothing.
 */
using UnityEngine;
using Polymer;

    public class AdManager : MonoBehaviour
    {
        

        void Start()
        {
        }

        void Update()
        {
            
        }
        
    }
