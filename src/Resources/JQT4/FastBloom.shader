// Placeholder for the bloom shader JQT4/FastBloom (art is not shipped; the engine stand-in draws nothing).
