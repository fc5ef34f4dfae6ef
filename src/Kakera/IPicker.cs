/*
 * Contract for an image picker shown with a title, output file name and maximum size.
 */
using UnityEngine;

namespace Kakera
{
    internal interface IPicker
    {
        void Show(string title, string outputFileName, int maxSize);
    }
}
