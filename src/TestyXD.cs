/*
 * Passes one fixed directory path to DirectoryHandler.Remove when Test is called.
 */
using System.Collections.Generic;
using DesktopAwoo.Utils;
using UnityEngine;

public class TestyXD : MonoBehaviour
{
    public void Test()
    {
        DirectoryHandler.Remove(@"C:\Users\cymelor\Documents\UnityProjects\OptAwoo5\DevPackages\Functions\ALICE");
    }
    
}
