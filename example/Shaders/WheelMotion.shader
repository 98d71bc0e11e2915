// Blank placeholder: the shader the wheel's motion-vector material is made from; it draws nothing here.
Shader "Hidden/Wheel Motion"
{
}
