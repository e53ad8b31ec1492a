global using Application = UnityEngine.Application;
