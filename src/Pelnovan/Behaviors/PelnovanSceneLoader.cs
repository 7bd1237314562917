/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behavior.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pelnovan.Behaviors {
  class PelnovanSceneLoader : MonoBehaviour {
  }
}
