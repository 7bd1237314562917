/*
 * An empty animator state behaviour with no overridden callbacks.
 */
using UnityEngine;

public class TestAnim : StateMachineBehaviour
{
}
