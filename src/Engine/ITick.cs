/*
 * A single-method contract whose implementers receive the elapsed time dt on each tick.
 */
namespace Engine
{
    /************************************************
    desc:	微端类设计的yield需要逐帧推进，可继承该类来连入更新链
    ************************************************/
    public interface ITick
    {
        void OnTick(float dt);
    }
}
