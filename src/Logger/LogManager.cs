/*
 * Sends messages to Unity's console only while EnableLog is true.
 */
using UnityEngine;

namespace Logger
{
    public partial class LogManager : MonoBehaviour
    {
        public static void Log( string message )
        {
            // Otherwise the message is dropped without any output.
            if( EnableLog )
            {
                Debug.Log( message );
            }
        }
    }
}
