/*
 * Empty concrete subclass of Vuforia's WordAbstractBehaviour that adds nothing to it.
 */
using UnityEngine;
using Vuforia;

namespace Vuforia
{
    public class WordBehaviour : WordAbstractBehaviour {

    }
}
