/*
 * Kind of input device: a controller or a mouse.
 */
namespace Archmage {
    public enum InputType {
        Controller,
        Mouse
    }
}
